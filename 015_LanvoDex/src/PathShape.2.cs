/*
 * Exposes a run of positioned glyph entries as vector geometry: per-glyph codes, paths,
 * transforms, positions and selection rectangles, plus a combined outline and bounds. Positions
 * are indexed 0..Count(), where index Count() means the end point after the last glyph. Derived
 * data is cached lazily: selection paths per index, the overall bounds and the outline. SetPoint,
 * SetTransform and SetVisible reset these caches and clear the affected selection slot, so the
 * next read recomputes them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathShape : IGeometryProvider
{
	/// <summary>
	/// Per-glyph visibility, all true at construction; hidden glyphs get no selection path and are
	/// left out of the outline.
	/// </summary>
	private bool[] visible;

	/// <summary>
	/// Pen position after the last glyph: its position shifted by its advance's X. For example,
	/// position (40, 12) with advance X 6 gives (46, 12). It stays default when there are no
	/// entries.
	/// </summary>
	private PointF endPoint;

	private ElementAttributes cachedAttributes;

	private IValueGrid valueGrid;

	private GlyphEntry[] glyphs;

	private RenderOptions2 options;

	private GraphicsPath outline;

	private RectangleF bounds;

	private RectangleF layoutBounds;

	/// <summary>
	/// Lazily built selection shapes, one slot per glyph; a null slot means the shape has not been
	/// built yet or was invalidated.
	/// </summary>
	private GraphicsPath[] selectionPaths;

	public PathShape(IValueGrid grid, GlyphEntry[] entries, RenderOptions2 renderOptions)
	{
		valueGrid = grid;
		glyphs = entries;
		options = renderOptions;
		outline = new GraphicsPath();
		layoutBounds = default(RectangleF);
		bounds = default(RectangleF);
		selectionPaths = new GraphicsPath[entries.Length];
		visible = new bool[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			visible[i] = true;
		}
		if (entries.Length > 0)
		{
			endPoint = entries[entries.Length - 1].GetPosition();
			endPoint = new PointF((float)((double)endPoint.X + (double)entries[entries.Length - 1].GetAdvance().X), (float)endPoint.Y);
		}
	}

	public int SegmentCode(int index)
	{
		// Out-of-range indices yield -1 instead of throwing.
		if (index < 0 || index > glyphs.Length - 1)
		{
			return -1;
		}
		return glyphs[index].GetCode();
	}

	/// <summary>
	/// Copies codes for glyphs start..start+length-1 into result, which is allocated when null. A
	/// caller-supplied array must hold at least length items. Invalid ranges return an empty array.
	/// </summary>
	public int[] GetSegmentCodes(int start, int length, int[] result)
	{
		if (start < 0)
		{
			return new int[0];
		}
		if (start + length > glyphs.Length)
		{
			return new int[0];
		}
		if (length < 0)
		{
			return new int[0];
		}
		if (result == null)
		{
			result = new int[length];
		}
		for (int i = start; i < start + length; i++)
		{
			result[i - start] = glyphs[i].GetCode();
		}
		return result;
	}

	public GraphicsPath GetSelectionPath(int index)
	{
		// No bounds check is made here, so an index outside 0..Count()-1 throws. A missing slot is
		// rebuilt only for visible glyphs, and hidden ones fall through to an empty path.
		if (selectionPaths[index] == null && visible[index])
		{
			BuildSelectionPaths();
		}
		if (selectionPaths[index] != null)
		{
			return selectionPaths[index];
		}
		return new GraphicsPath();
	}

	public Matrix GetTransform(int index)
	{
		if (index < 0 || index > glyphs.Length - 1)
		{
			return new Matrix();
		}
		return glyphs[index].Transform;
	}

	public GraphicsPath GetPath(int index)
	{
		if (index < 0 || index > glyphs.Length - 1)
		{
			return new GraphicsPath();
		}
		return glyphs[index].Path;
	}

	public RectangleF ComputeLayoutBounds(TextBuffer buffer)
	{
		buffer.FirstChar();
		// The attribute key comes from PdfNamedAction.b. When the attributes equal the cached
		// copy, the stored rectangle is returned without any other work.
		ElementAttributes attributes = (ElementAttributes)buffer.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 14));
		if (ElementAttributes.AreEqual(attributes, cachedAttributes))
		{
			return layoutBounds;
		}
		if (layoutBounds.IsEmpty)
		{
			layoutBounds = default(RectangleF);
		}
		// A copy is stored, so later changes to the buffer's attribute object do not affect the
		// equality check.
		cachedAttributes = new ElementAttributes(attributes);
		return layoutBounds;
	}

	private void BuildSelectionPaths()
	{
		// Line height comes from the grid's metrics when a grid is set, with the second value
		// forced non-negative. Otherwise it is measured from the glyph segments below.
		float ascent = 0f;
		float descent = 0f;
		if (valueGrid != null)
		{
			GlyphMetrics2 metrics = new GlyphMetrics2();
			ascent = metrics.GetAdvance();
			descent = metrics.GetAscent();
			if (descent < 0f)
			{
				descent = -descent;
			}
		}
		if (ascent == 0f)
		{
			float maxAscent = 0f;
			float maxDescent = 0f;
			for (int i = 0; i < Count(); i++)
			{
				if (!visible[i])
				{
					continue;
				}
				PathSegment2 segment = GetSegmentSlice(i);
				if (segment == null)
				{
					continue;
				}
				RectangleF segmentBounds = segment.GetBounds();
				// Segment bounds sit around a baseline at y=0. For Y=-8 and Height=11, ascent is 8
				// and descent is 3. The maxima over all visible glyphs are kept.
				ascent = -segmentBounds.Y;
				descent = segmentBounds.Height - ascent;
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
		GraphicsPath[] paths = new GraphicsPath[Count()];
		bool[] joined = new bool[Count()];
		float minWidth = -1f;
		float minHeight = -1f;
		for (int i = 0; i < Count(); i++)
		{
			if (!visible[i])
			{
				paths[i] = null;
				continue;
			}
			PathSegment2 segment = GetSegmentSlice(i);
			RectangleF cell = new RectangleF(0f, -ascent, segment.GetWidth(), ascent + descent);
			if (cell.Y <= 0f && cell.X <= 0f)
			{
				// The first glyph that meets the condition is marked joined, and each later one
				// copies the flag of its predecessor.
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
		GraphicsPath union = new GraphicsPath();
		for (int i = 0; i < Count(); i++)
		{
			if (paths[i] != null)
			{
				union.AddRectangle(paths[i].GetBounds());
			}
		}
		RectangleF unionBounds = union.GetBounds();
		// The combined bounds decide the direction. A short union stretches each selection to the
		// full union height, and otherwise each selection is stretched to the full union width.
		if (unionBounds.Height < minHeight * 1.5)
		{
			for (int i = 0; i < Count(); i++)
			{
				if (joined[i] || paths[i] == null)
				{
					continue;
				}
				RectangleF current = paths[i].GetBounds();
				float left = current.X;
				float width = current.Width;
				if (i < Count() - 1 && paths[i + 1] != null)
				{
					RectangleF next = paths[i + 1].GetBounds();
					if (next.X > left)
					{
						float gap = next.X - left;
						// A neighbour gap within ±15% of the glyph's own extent closes half the
						// difference. For width 10 and a next glyph 11 to the right, the width
						// becomes 10.5.
						if (gap < width * 1.15 && gap > width * 0.85)
						{
							width += (gap - width) * 0.5f;
						}
					}
				}
				paths[i].AddRectangle(new RectangleF(left, unionBounds.Y, width, unionBounds.Height));
			}
		}
		else if (unionBounds.Width < minWidth * 1.5)
		{
			for (int i = 0; i < Count(); i++)
			{
				if (joined[i] || paths[i] == null)
				{
					continue;
				}
				RectangleF current = paths[i].GetBounds();
				float top = current.Y;
				float height = current.Height;
				if (i < Count() - 1 && paths[i + 1] != null)
				{
					RectangleF next = paths[i + 1].GetBounds();
					if (next.Y > top)
					{
						float gap = next.Y - top;
						if (gap < height * 1.15 && gap > height * 0.85)
						{
							height += (gap - height) * 0.5f;
						}
					}
				}
				paths[i].AddRectangle(new RectangleF(unionBounds.X, top, unionBounds.Width, height));
			}
		}
		Array.Copy(paths, 0, selectionPaths, 0, Count());
	}

	public IValueGrid ValueGrid()
	{
		return valueGrid;
	}

	public RenderOptions2 Options()
	{
		return options;
	}

	public PathSegment2 GetSegmentSlice(int index)
	{
		if (index < 0 || index > glyphs.Length - 1)
		{
			return new PathSegment2();
		}
		// Glyphs that have a successor and a grid get a segment built from the pair values of
		// their code and the next glyph's code. The last glyph, or any glyph when no grid is set,
		// uses its stored segment.
		if (index < glyphs.Length - 1 && valueGrid != null)
		{
			float adjustment = valueGrid.GetAdjustment(glyphs[index].GetCode(), glyphs[index + 1].GetCode());
			float value = valueGrid.GetValue(glyphs[index].GetCode(), glyphs[index + 1].GetCode());
			return glyphs[index].CreateSegment(adjustment, value);
		}
		return glyphs[index].Segment;
	}

	public GraphicsPath GetRawPath(int index)
	{
		if (index < 0)
		{
			return new GraphicsPath();
		}
		if (index > glyphs.Length - 1)
		{
			return new GraphicsPath();
		}
		return glyphs[index].Path;
	}

	public RectangleF GetPathBounds(int index)
	{
		return GetSelectionPath(index).GetBounds();
	}

	public PointF GetPoint(int index)
	{
		// Index Count() addresses the end point, so one past the last glyph is valid here.
		if (index == glyphs.Length)
		{
			return endPoint;
		}
		if (index >= 0 && index <= glyphs.Length - 1)
		{
			return glyphs[index].GetPosition();
		}
		return PointF.Empty;
	}

	/// <summary>
	/// Writes x,y pairs into result, which is allocated as length*2 floats when null. A range that
	/// reaches index Count() puts the end point in the last pair. For 3 glyphs with start=2 and
	/// length=2, glyph 2 fills result[0..1] and the end point fills result[2..3].
	/// </summary>
	public float[] GetPoints(int start, int length, float[] result)
	{
		if (start < 0)
		{
			return new float[0];
		}
		if (length < 0)
		{
			return new float[0];
		}
		if (start + length > glyphs.Length + 1)
		{
			return new float[0];
		}
		if (result == null)
		{
			result = new float[length * 2];
		}
		if (start + length == glyphs.Length + 1)
		{
			length--;
			result[length * 2] = endPoint.X;
			result[length * 2 + 1] = endPoint.Y;
		}
		for (int i = start; i < start + length; i++)
		{
			PointF pointF = glyphs[i].GetPosition();
			result[(i - start) * 2] = pointF.X;
			result[(i - start) * 2 + 1] = pointF.Y;
		}
		return result;
	}

	public RectangleF Bounds()
	{
		// An empty rectangle signals that the bounds must be rebuilt from every selection path.
		// Building them may in turn fill in missing selection slots.
		if (bounds.IsEmpty)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			for (int i = 0; i < Count(); i++)
			{
				graphicsPath.AddPath(GetSelectionPath(i), connect: false);
			}
			bounds = graphicsPath.GetBounds();
		}
		return bounds;
	}

	public int Count()
	{
		if (glyphs == null)
		{
			return 0;
		}
		return glyphs.Length;
	}

	public GraphicsPath Outline()
	{
		// Rebuilds only when the field is null, from the paths of visible glyphs that have one.
		if (outline == null)
		{
			outline = new GraphicsPath();
			for (int i = 0; i < glyphs.Length; i++)
			{
				if (!visible[i])
				{
					continue;
				}
				GraphicsPath glyphPath = glyphs[i].Path;
				if (glyphPath != null)
				{
					outline.AddPath(glyphPath, connect: false);
				}
			}
		}
		return outline;
	}

	public GraphicsPath GetTranslatedOutline(float offsetX, float offsetY)
	{
		Matrix matrix = new Matrix();
		matrix.Translate(offsetX, offsetY);
		// Transforms the cached outline object itself and returns that same instance, not a copy.
		GraphicsPath graphicsPath = outline;
		graphicsPath.Transform(matrix);
		return graphicsPath;
	}

	public void SetVisible(int index, bool value)
	{
		if (value != visible[index])
		{
			outline = new GraphicsPath();
			layoutBounds = default(RectangleF);
			bounds = default(RectangleF);
			visible[index] = value;
			selectionPaths[index] = null;
		}
	}

	public bool IsVisible(int index)
	{
		return visible[index];
	}

	/// <summary>
	/// Clamps the range to valid indices, inclusive at both ends. A glyph with code -1 counts as
	/// one character, and any other glyph counts the length of its text. Codes 5 with text "fi" and
	/// -1 give 3.
	/// </summary>
	public int CountCharacters(int start, int end)
	{
		if (start < 0)
		{
			start = 0;
		}
		if (end > glyphs.Length - 1)
		{
			end = glyphs.Length - 1;
		}
		int count = 0;
		for (int i = start; i <= end; i++)
		{
			GlyphEntry glyph = glyphs[i];
			if (glyph.GetCode() != -1)
			{
				string text = glyph.GetText();
				count += text.Length;
			}
			else
			{
				count++;
			}
		}
		return count;
	}

	public RectangleF OutlineBounds()
	{
		return Outline().GetBounds();
	}

	public void SetPoint(int index, PointF point)
	{
		// Moving the end point changes no glyph, so the caches are left untouched.
		if (index == glyphs.Length)
		{
			endPoint = point;
			return;
		}
		if (index < 0 || index > glyphs.Length - 1)
		{
			return;
		}
		outline = new GraphicsPath();
		layoutBounds = default(RectangleF);
		glyphs[index].SetPosition(point);
		selectionPaths[index] = null;
		bounds = default(RectangleF);
	}

	public void SetTransform(int index, Matrix transform)
	{
		if (index >= 0 && index <= glyphs.Length - 1)
		{
			outline = new GraphicsPath();
			layoutBounds = default(RectangleF);
			bounds = default(RectangleF);
			glyphs[index].Transform = transform;
			selectionPaths[index] = null;
		}
	}
}
