/*
 * Lays out a run of glyphs taken from a glyph source and lazily builds, per glyph, metrics, a
 * transformed path, an outline and a fill path, caching each in an array indexed by glyph. Callers
 * place glyphs through SetOrigin, SetMatrix and SetVisible, and each setter clears that glyph's
 * caches plus the shared combined path and bounds so they are rebuilt on the next request.
 * CombinedPath joins the paths of visible glyphs, ContentBounds and GetFillPath both run
 * ComputeFillPaths, and ComputeBounds caches a rectangle keyed on the last link action read from a
 * document context. The path builders read a character from the context at its current position
 * plus the glyph index.
 */
using LanvoDex;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PageLayout : IPageLayout
{
	private GlyphSource glyphSource;
	private GlyphTransformer transformer;
	/// <summary>
	/// Per-glyph caches here and below stay null until first requested and are set back to null by
	/// the setters for the glyph they touch.
	/// </summary>
	private GraphicsPath[] glyphPaths;
	private GraphicsPath[] outlines;
	/// <summary>
	/// Every glyph starts visible; hidden glyphs are left out of the combined path and get no fill
	/// path.
	/// </summary>
	private bool[] visible;
	private GlyphMetrics[] glyphMetrics;
	private GraphicsPath combinedPath;
	/// <summary>
	/// These three rectangles use IsEmpty as the "not yet computed" marker, so the setters reset
	/// them to default.
	/// </summary>
	private RectangleF bounds;
	private RectangleF contentBounds;
	private RectangleF linkBounds;
	private float scale;
	private float ascent;
	private float descent;
	/// <summary>
	/// Copy of the action last accepted by ComputeBounds, used to detect an unchanged request.
	/// </summary>
	private LinkAction lastAction;
	private static readonly bool initialized;
	private DocumentContext2 context;
	/// <summary>
	/// Starts empty, so any index past its end falls back to a default origin and zero width.
	/// </summary>
	private PointF[] positions;
	/// <summary>
	/// Holds one more slot than there are glyphs; SetOrigin accepts index equal to GlyphCount for
	/// this trailing slot.
	/// </summary>
	private PointF[] origins;
	private Matrix[] matrices;
	private GraphicsPath[] fillPaths;

	public PageLayout(GlyphSource source, GlyphTransformer glyphTransformer, float scaleFactor, DocumentContext2 documentContext)
	{
		glyphSource = source;
		transformer = glyphTransformer;
		scale = scaleFactor;
		context = documentContext;
		// The sum of ascent and descent becomes the height of every glyph's metrics in GetSegment.
		FontMetrics3 fontMetrics = new FontMetrics3();
		ascent = fontMetrics.GetAscent();
		descent = fontMetrics.GetDescent();
		combinedPath = null;
		int num = source.GetGlyphCount();
		origins = new PointF[num + 1];
		matrices = new Matrix[num];
		glyphPaths = new GraphicsPath[num];
		outlines = new GraphicsPath[num];
		fillPaths = new GraphicsPath[num];
		visible = new bool[num];
		glyphMetrics = new GlyphMetrics[num];
		bounds = default(RectangleF);
		contentBounds = default(RectangleF);
		linkBounds = default(RectangleF);
		for (int i = 0; i < num; i++)
		{
			visible[i] = true;
		}
		positions = new PointF[0];
	}

	public virtual IGlyphTransformer Transformer()
	{
		return transformer;
	}

	IGlyphTransformer IPageLayout.Transformer()
	{
		return Transformer();
	}

	public virtual CultureContext Glyphs()
	{
		return glyphSource.GetCulture();
	}

	public virtual int GetGlyphIndex(int index)
	{
		return glyphSource.GetGlyphIndex(index);
	}

	int IPageLayout.GetGlyphIndex(int index)
	{
		return GetGlyphIndex(index);
	}

	public virtual int[] ReadIndices(int start, int count, int[] result)
	{
		return glyphSource.ReadIndices(start, count, result);
	}

	/// <summary>
	/// Builds metrics once per glyph; the width is the X distance to the next position times scale,
	/// for example positions 10 and 14 with scale 2 give width 8.
	/// </summary>
	public virtual GlyphMetrics GetSegment(int index)
	{
		if (glyphMetrics[index] == null)
		{
			PointF o = default(PointF);
			if (positions.Length - 1 >= index)
			{
				o = positions[index];
			}
			char c = context.GetChar(context.GetPosition() + index);
			context.SetPosition(context.GetPosition());
			GlyphTransformer.Apply(transformer, c, glyphSource, index, o);
			RectangleF rectangleF = default(RectangleF);
			RectangleF rectangleF2 = new RectangleF(rectangleF.X * scale, rectangleF.Y * scale, rectangleF.Width * scale, rectangleF.Height * scale);
			float num = 0f;
			if (positions.Length - 1 >= index)
			{
				num = positions[index + 1].X - positions[index].X;
			}
			glyphMetrics[index] = new GlyphMetrics(true, num * scale, ascent + descent, rectangleF2, GlyphMetrics.DefaultStyle);
		}
		return glyphMetrics[index];
	}

	public virtual GraphicsPath GetGlyphPath(int index)
	{
		if (glyphPaths[index] == null)
		{
			PointF o = default(PointF);
			if (positions.Length - 1 >= index)
			{
				o = positions[index];
			}
			char c = context.GetChar(context.GetPosition() + index);
			context.SetPosition(context.GetPosition());
			GlyphTransformer.Apply(transformer, c, glyphSource, index, o);
			GraphicsPath graphicsPath = new GraphicsPath();
			Matrix matrix = new Matrix();
			// A stored matrix is used by reference, so the Scale call below also changes the
			// matrix held in matrices; Scale prepends by default, so scaling applies before the
			// glyph's own transform.
			Matrix matrix2 = GetMatrix(index);
			if (matrix2 != null)
			{
				matrix = matrix2;
			}
			matrix.Scale(scale, scale);
			graphicsPath.Transform(matrix);
			glyphPaths[index] = graphicsPath;
		}
		return glyphPaths[index];
	}

	GraphicsPath IPageLayout.GetGlyphPath(int index)
	{
		return GetGlyphPath(index);
	}

	static PageLayout()
	{
		initialized = false;
	}

	internal static bool IsInitialized()
	{
		return initialized;
	}

	public virtual RectangleF GetGlyphBounds(int index)
	{
		return this.GetFillPath(index).GetBounds();
	}

	RectangleF IPageLayout.GetGlyphBounds(int index)
	{
		return GetGlyphBounds(index);
	}

	public virtual PointF GetOrigin(int index)
	{
		return origins[index];
	}

	PointF IPageLayout.GetOrigin(int index)
	{
		return GetOrigin(index);
	}

	/// <summary>
	/// Writes origins as interleaved X and Y pairs starting at result[0]; start 2 and count 2 give
	/// o2.X, o2.Y, o3.X, o3.Y. A supplied array must hold at least count * 2 values.
	/// </summary>
	public virtual float[] FlattenOrigins(int start, int count, float[] result)
	{
		if (result == null)
		{
			result = new float[count * 2];
		}
		for (int i = start; i < start + count; i++)
		{
			PointF pointF = GetOrigin(i);
			result[(i - start) * 2] = pointF.X;
			result[(i - start) * 2 + 1] = pointF.Y;
		}
		return result;
	}

	public virtual Matrix GetMatrix(int index)
	{
		return matrices[index];
	}

	Matrix IPageLayout.GetMatrix(int index)
	{
		return GetMatrix(index);
	}

	public virtual GraphicsPath GetOutline(int index)
	{
		if (outlines[index] == null)
		{
			PointF o = default(PointF);
			if (positions.Length - 1 >= index)
			{
				o = positions[index];
			}
			char c = context.GetChar(context.GetPosition() + index);
			context.SetPosition(context.GetPosition());
			GlyphTransformer.Apply(transformer, c, glyphSource, index, o);
			Matrix matrix = new Matrix();
			Matrix matrix2 = GetMatrix(index);
			if (matrix2 != null)
			{
				matrix = matrix2;
			}
			matrix.Scale(scale, scale);
			if (outlines[index] != null)
			{
				outlines[index].Transform(matrix);
			}
		}
		return outlines[index];
	}

	GraphicsPath IPageLayout.GetOutline(int index)
	{
		return GetOutline(index);
	}

	public virtual int GlyphCount()
	{
		return glyphSource.GetGlyphCount();
	}

	int IPageLayout.GlyphCount()
	{
		return GlyphCount();
	}

	/// <summary>
	/// Built once from visible glyphs only; connect false keeps each glyph as separate figures.
	/// </summary>
	public virtual GraphicsPath CombinedPath()
	{
		if (combinedPath == null)
		{
			combinedPath = new GraphicsPath();
			for (int i = 0; i < GlyphCount(); i++)
			{
				if (visible[i])
				{
					combinedPath.AddPath(GetGlyphPath(i), connect: false);
				}
			}
		}
		return combinedPath;
	}

	GraphicsPath IPageLayout.CombinedPath()
	{
		return CombinedPath();
	}

	/// <summary>
	/// Transforms the cached combined path itself, so offsets add up across calls and also show in
	/// later CombinedPath results.
	/// </summary>
	public virtual GraphicsPath TranslatedPath(float dx, float dy)
	{
		GraphicsPath graphicsPath = CombinedPath();
		Matrix matrix = new Matrix();
		matrix.Translate(dx, dy);
		graphicsPath.Transform(matrix);
		return graphicsPath;
	}

	public virtual RectangleF Bounds()
	{
		if (bounds.IsEmpty)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			bounds = graphicsPath.GetBounds();
		}
		return bounds;
	}

	RectangleF IPageLayout.Bounds()
	{
		return Bounds();
	}

	public virtual void SetOrigin(int index, PointF origin)
	{
		origins[index].X = origin.X;
		origins[index].Y = origin.Y;
		combinedPath = new GraphicsPath();
		bounds = default(RectangleF);
		contentBounds = default(RectangleF);
		linkBounds = default(RectangleF);
		// The trailing origin slot has no per-glyph caches, so only real glyph indices clear them.
		if (index != GlyphCount())
		{
			outlines[index] = null;
			fillPaths[index] = null;
			glyphPaths[index] = null;
			glyphMetrics[index] = null;
		}
	}

	public virtual void SetMatrix(int index, Matrix matrix)
	{
		matrices[index] = matrix;
		combinedPath = new GraphicsPath();
		bounds = default(RectangleF);
		outlines[index] = null;
		fillPaths[index] = null;
		glyphPaths[index] = null;
		glyphMetrics[index] = null;
		contentBounds = default(RectangleF);
		linkBounds = default(RectangleF);
	}

	public virtual void SetVisible(int index, bool isVisible)
	{
		// Only a real change of the flag invalidates caches.
		if (isVisible != visible[index])
		{
			visible[index] = isVisible;
			combinedPath = new GraphicsPath();
			bounds = default(RectangleF);
			outlines[index] = null;
			fillPaths[index] = null;
			glyphPaths[index] = null;
			glyphMetrics[index] = null;
			contentBounds = default(RectangleF);
			linkBounds = default(RectangleF);
		}
	}

	private void ComputeFillPaths()
	{
		// array collects each glyph's fill path; array2 marks glyphs that the padding passes below
		// must skip.
		GraphicsPath[] array = new GraphicsPath[GlyphCount()];
		bool[] array2 = new bool[GlyphCount()];
		// Largest glyph width and height seen so far, starting at -1 so the first real glyph
		// replaces them.
		float num = -1f;
		float num2 = -1f;
		for (int i = 0; i < GlyphCount(); i++)
		{
			if (!visible[i])
			{
				array[i] = null;
				continue;
			}
			Matrix matrix = GetMatrix(i);
			GlyphMetrics metrics = GetSegment(i);
			float num3 = 0f;
			// The box sits above the baseline at -ascent, and dividing by scale undoes the scaling
			// GetSegment applied.
			float num4 = (0f - ascent) / scale;
			float num5 = metrics.Width / scale;
			float num6 = metrics.Height / scale;
			RectangleF rect = new RectangleF(num3, num4, num5, num6);
			// A glyph with no size keeps a null path and takes its skip flag from the previous
			// glyph, or true if it is first.
			if (rect.Width <= 0f && rect.Height <= 0f)
			{
				if (i <= 0)
				{
					array2[i] = true;
				}
				else
				{
					array2[i] = array2[i - 1];
				}
				continue;
			}
			PointF topLeft = new PointF(rect.X, rect.Y);
			PointF topRight = new PointF(rect.Width, rect.Y);
			PointF bottomLeft = new PointF(rect.X, rect.Height);
			GetOrigin(i);
			Matrix matrix2 = new Matrix();
			if (matrix != null)
			{
				matrix2 = matrix;
			}
			matrix2.Scale(scale, scale);
			array[i].Transform(matrix2);
			PointF pointF = default(PointF);
			PointF pointF2 = default(PointF);
			PointF pointF3 = default(PointF);
			matrix2.TransformPoints(new PointF[] { topLeft, pointF });
			matrix2.TransformPoints(new PointF[] { topRight, pointF2 });
			matrix2.TransformPoints(new PointF[] { bottomLeft, pointF3 });
			float num7 = pointF.X - pointF2.X;
			float num8 = pointF.X - pointF3.X;
			float num9 = pointF.Y - pointF2.Y;
			float num10 = pointF.Y - pointF3.Y;
			// The flag is false when the differences between pointF and pointF2 or pointF3 match
			// either axis-aligned pattern within 0.001, and true otherwise.
			if (Math.Abs(num7) < 0.001 && Math.Abs(num10) < 0.001)
			{
				array2[i] = false;
			}
			else if (Math.Abs(num8) < 0.001 && Math.Abs(num9) < 0.001)
			{
				array2[i] = false;
			}
			else
			{
				array2[i] = true;
			}
			RectangleF glyphBounds = array[i].GetBounds();
			if (glyphBounds.Width > num)
			{
				num = glyphBounds.Width;
			}
			if (glyphBounds.Height > num2)
			{
				num2 = glyphBounds.Height;
			}
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		for (int j = 0; j < GlyphCount(); j++)
		{
			if (array[j] != null)
			{
				graphicsPath.AddPath(array[j], connect: false);
			}
		}
		// Union of all non-null glyph paths; it decides whether the run reads as a line or as a
		// column.
		contentBounds = graphicsPath.GetBounds();
		// A union less than 1.5 times the tallest glyph is treated as one horizontal line, and
		// each unskipped glyph gets a rectangle spanning the full content height.
		if (contentBounds.Height < num2 * 1.5)
		{
			for (int k = 0; k < GlyphCount(); k++)
			{
				if (array2[k] || array[k] == null)
				{
					continue;
				}
				RectangleF current = array[k].GetBounds();
				float x = current.X;
				float width = current.Width;
				if (k < GlyphCount() - 1 && array[k + 1] != null)
				{
					RectangleF next = array[k + 1].GetBounds();
					if (next.X > x)
					{
						float gap = next.X - x;
						// Pads toward a neighbour whose start lies within 15% of the glyph width:
						// width 10 and gap 10.8 give half 0.4, so the rectangle grows to 10.4.
						// next is a RectangleF copy, so changing it leaves the neighbour's path as
						// it is.
						if (gap < width * 1.15 && gap > width * 0.85)
						{
							float half = (gap - width) * 0.5f;
							width += half;
							next.X -= half;
							next.Width += half;
						}
					}
				}
				array[k].AddRectangle(new RectangleF(x, contentBounds.Y, width, contentBounds.Height));
			}
		}
		else if (contentBounds.Width < num * 1.5)
		{
			for (int m = 0; m < GlyphCount(); m++)
			{
				if (array2[m] || array[m] == null)
				{
					continue;
				}
				RectangleF current = array[m].GetBounds();
				float y = current.Y;
				float height = current.Height;
				if (m < GlyphCount() - 1 && array[m + 1] != null)
				{
					RectangleF next = array[m + 1].GetBounds();
					if (next.Y > y)
					{
						float gap = next.Y - y;
						if (gap < height * 1.15 && gap > height * 0.85)
						{
							float half = (gap - height) * 0.5f;
							height += half;
							next.Y -= half;
							next.Height += half;
						}
					}
				}
				array[m].AddRectangle(new RectangleF(contentBounds.X, y, contentBounds.Width, height));
			}
		}
		// Overwrites every slot, so hidden glyphs end up with a null fill path.
		Array.Copy(array, 0, fillPaths, 0, GlyphCount());
	}

	public virtual RectangleF ContentBounds()
	{
		// An empty union leaves contentBounds empty, so the fill paths are rebuilt on every call.
		if (contentBounds.IsEmpty)
		{
			ComputeFillPaths();
		}
		return contentBounds;
	}

	RectangleF IPageLayout.ContentBounds()
	{
		return ContentBounds();
	}

	public virtual bool IsVisible(int index)
	{
		return visible[index];
	}

	public virtual RectangleF ComputeBounds(DocumentContext2 documentContext)
	{
		// The context is reset before the action is read under its key.
		documentContext.Reset();
		LinkAction action = (LinkAction)documentContext.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 6));
		// An action equal to the last accepted one returns the cached rectangle without rework.
		if (LinkAction.AreEqual(action, lastAction))
		{
			return linkBounds;
		}
		// Null or inactive actions return an empty rectangle and leave lastAction and linkBounds
		// untouched.
		if (action == null)
		{
			return default(RectangleF);
		}
		if (!action.IsActive)
		{
			return default(RectangleF);
		}
		lastAction = new LinkAction(action);
		GraphicsPath graphicsPath = null;
		if (action.Target != null)
		{
			// Reads the combinedPath field directly, so the bounds come from whatever combined
			// path is cached at the time.
			graphicsPath = combinedPath;
			linkBounds = graphicsPath.GetBounds();
		}
		if (linkBounds.IsEmpty)
		{
			return default(RectangleF);
		}
		// A rectangle with zero width or height is cleared to empty.
		if (linkBounds.Width == 0f || linkBounds.Height == 0f)
		{
			linkBounds = default(RectangleF);
		}
		return linkBounds;
	}

	public virtual GraphicsPath GetFillPath(int index)
	{
		// Fill paths are computed only for visible glyphs that lack one; otherwise a new empty
		// path is returned on each call.
		if (fillPaths[index] == null && visible[index])
		{
			ComputeFillPaths();
		}
		if (fillPaths[index] != null)
		{
			return fillPaths[index];
		}
		return new GraphicsPath();
	}

	GraphicsPath IPageLayout.GetFillPath(int index)
	{
		return GetFillPath(index);
	}
}
