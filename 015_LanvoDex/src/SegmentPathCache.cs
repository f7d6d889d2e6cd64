/*
 * Caches drawing geometry for an array of glyph runs, treated as indexed segments that can each be
 * switched on or off. Getters build the combined outline, per-segment outlines and bounds lazily
 * from the glyphs and keep the results in fields. The setters for enabled state, position and
 * matrix reset those cached fields, so the next read recomputes them. Segment outlines come from
 * RebuildSegmentPaths, which sizes every segment from shared ascent and descent values taken from
 * CharMetrics or from each segment's PaddedBox.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SegmentPathCache : IPathProvider
{
	/// <summary>
	/// One flag per glyph, all set to true by the constructor; disabled segments are left out of
	/// the outline, the bounds and the rebuilt paths.
	/// </summary>
	private bool[] segmentEnabled;

	/// <summary>
	/// Position one past the last glyph, read and written through index glyphs.Length by GetPoint,
	/// SetSegmentPoint and CopySegmentPoints.
	/// </summary>
	private PointF endPoint;

	/// <summary>
	/// Copy of the document info used for the last ComputeBounds result; an equivalent info makes
	/// ComputeBounds return the stored bounds.
	/// </summary>
	private DocumentInfo2 lastInfo;

	private IFloatProvider provider;

	private GlyphRun[] glyphs;

	private GraphicsPath outline;

	private RectangleF combinedBounds;

	private RectangleF bounds;

	private GraphicsPath[] segmentPaths;

	LocaleSettings locale;

	public SegmentPathCache(IFloatProvider provider, GlyphRun[] glyphs, LocaleSettings locale)
	{
		this.provider = provider;
		this.glyphs = glyphs;
		this.locale = locale;
		outline = new GraphicsPath();
		bounds = default(RectangleF);
		combinedBounds = default(RectangleF);
		segmentPaths = new GraphicsPath[glyphs.Length];
		segmentEnabled = new bool[glyphs.Length];
		for (int i = 0; i < glyphs.Length; i++)
		{
			segmentEnabled[i] = true;
		}
		if (glyphs.Length > 0)
		{
			// The end point takes the last glyph's position and shifts X by that glyph's origin X;
			// an empty glyph array leaves it at (0,0).
			endPoint = glyphs[glyphs.Length - 1].ReadPosition();
			endPoint = new PointF((float)(endPoint.X + glyphs[glyphs.Length - 1].ReadOrigin().X), (float)endPoint.Y);
		}
	}

	public IFloatProvider Provider
	{
		get
		{
			return provider;
		}
	}

	public LocaleSettings Context
	{
		get
		{
			return locale;
		}
	}

	public int Count
	{
		get
		{
			if (glyphs != null)
			{
				return glyphs.Length;
			}
			return 0;
		}
	}

	public GraphicsPath Outline
	{
		get
		{
			if (outline != null)
			{
				return outline;
			}
			// When the stored path is null, it is built by appending each enabled glyph's path
			// without connecting figures; glyphs whose path is null are skipped.
			outline = new GraphicsPath();
			for (int i = 0; i < glyphs.Length; i++)
			{
				if (segmentEnabled[i])
				{
					GraphicsPath path = glyphs[i].Path;
					if (path != null)
					{
						outline.AddPath(path, false);
					}
				}
			}
			return outline;
		}
	}

	public RectangleF Bounds
	{
		get
		{
			// Not cached: each read asks the outline for its bounds again.
			return Outline.GetBounds();
		}
	}

	public RectangleF CombinedBounds
	{
		get
		{
			// A non-empty stored value is returned as is; an empty one causes the work below to
			// run again on the next read.
			if (!combinedBounds.IsEmpty)
			{
				return combinedBounds;
			}
			GraphicsPath path = new GraphicsPath();
			for (int i = 0; i < Count; i++)
			{
				// Visiting every segment outline makes RebuildSegmentPaths run for any enabled
				// segment that has no stored path.
				GetSegmentOutline(i);
			}
			combinedBounds = path.GetBounds();
			return combinedBounds;
		}
	}

	public int GetSegmentValue(int index)
	{
		// Both ends are rejected with -1: with 3 glyphs, indexes -1 and 3 give -1 and 0 to 2 give
		// the glyph code.
		if (index < 0)
		{
			return -1;
		}
		if (index > glyphs.Length - 1)
		{
			return -1;
		}
		return glyphs[index].ReadCode();
	}

	public int[] CopySegmentValues(int start, int length, int[] values)
	{
		if (length >= 0)
		{
			if (start >= 0)
			{
				if (start + length <= glyphs.Length)
				{
					// A caller-supplied array must hold at least length items; for example start
					// 2, length 3 over 5 glyphs writes the codes of glyphs 2, 3 and 4 into
					// values[0..2].
					if (values == null)
					{
						values = new int[length];
					}
					int i;
					for (i = start; i < start + length; i++)
					{
						values[i - start] = glyphs[i].ReadCode();
					}
					return values;
				}
				return new int[0];
			}
			return new int[0];
		}
		return new int[0];
	}

	public GraphicsPath GetSegmentOutline(int index)
	{
		// The index is not range-checked here. A missing path for an enabled segment rebuilds the
		// paths of all segments, not only this one.
		if (segmentPaths[index] == null && segmentEnabled[index])
		{
			RebuildSegmentPaths();
		}
		if (segmentPaths[index] == null)
		{
			// Disabled segments, and segments still without a path after the rebuild, get a fresh
			// empty path that is not stored.
			return new GraphicsPath();
		}
		return segmentPaths[index];
	}

	public Matrix GetSegmentMatrix(int index)
	{
		if (index >= 0 && index <= glyphs.Length - 1)
		{
			return glyphs[index].Transform;
		}
		return new Matrix();
	}

	public GraphicsPath GetPath(int index)
	{
		if (index >= 0 && index <= glyphs.Length - 1)
		{
			return glyphs[index].Path;
		}
		return new GraphicsPath();
	}

	public RectangleF ComputeBounds(TextCursor cursor)
	{
		// The cursor is moved to its first character before the property is read, so the info
		// always comes from that position.
		cursor.FirstChar();
		DocumentInfo2 info;
		if (DocumentInfo2.AreEquivalent(info = (DocumentInfo2)cursor.GetProperty(LanvoDex.Actions.PdfNamedAction.b("", 9)), lastInfo))
		{
			return bounds;
		}
		if (info.IsActive)
		{
			for (int i = 0; i < Count; i++)
			{
				if (segmentEnabled[i])
				{
					RectangleF glyphBounds = glyphs[i].Bounds;
					if (!glyphBounds.IsEmpty)
					{
						// Glyph bounds are united with the value already held in bounds, and empty
						// glyph bounds are skipped.
						bounds = RectangleF.Union(bounds, glyphBounds);
					}
				}
			}
		}
		if (bounds.IsEmpty)
		{
			bounds = default(RectangleF);
		}
		lastInfo = new DocumentInfo2(info);
		return bounds;
	}

	private void RebuildSegmentPaths()
	{
		float ascent = 0f;
		float descent = 0f;
		if (provider != null)
		{
			CharMetrics metrics = new CharMetrics();
			ascent = metrics.ReadAdvance();
			descent = metrics.ReadBearing();
			// Descent is kept positive so that ascent + descent gives a height.
			if (descent < 0f)
			{
				descent = -descent;
			}
		}
		if (ascent == 0f)
		{
			float maxAscent = 0f;
			float maxDescent = 0f;
			for (int i = 0; i < Count; i++)
			{
				if (!segmentEnabled[i])
				{
					continue;
				}
				PaddedBox box = BuildSegmentGeometry(i);
				if (box == null)
				{
					continue;
				}
				RectangleF boxBounds = box.Bounds();
				// Box Y lies above the baseline, so for example Y = -8 and Height = 10 give ascent
				// 8 and descent 2; the largest of each over all enabled segments is kept.
				ascent = -boxBounds.Y;
				descent = boxBounds.Height - ascent;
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
		GraphicsPath[] paths = new GraphicsPath[Count];
		bool[] linked = new bool[Count];
		float minWidth = -1f;
		float minHeight = -1f;
		for (int i = 0; i < Count; i++)
		{
			if (segmentEnabled[i])
			{
				GetSegmentMatrix(i);
				PaddedBox box = BuildSegmentGeometry(i);
				RectangleF rect = new RectangleF(0f, -ascent, box.Width(), ascent + descent);
				// For i = 0 the flag is set; later segments copy the flag of the segment before
				// them, so a run of linked segments stays linked.
				if (rect.Y <= 0f && rect.X <= 0f)
				{
					if (i <= 0)
					{
						linked[i] = true;
					}
					else
					{
						linked[i] = linked[i - 1];
					}
				}
			}
			else
			{
				paths[i] = null;
			}
		}
		GraphicsPath merged = new GraphicsPath();
		for (int i = 0; i < Count; i++)
		{
			if (paths[i] != null)
			{
				merged.AddRectangle(paths[i].GetBounds());
			}
		}
		RectangleF mergedBounds = merged.GetBounds();
		// When the merged extent is shorter than 1.5 times minHeight, segments are treated as a
		// horizontal run and each gets a rectangle spanning the merged height.
		if (mergedBounds.Height < minHeight * 1.5)
		{
			for (int i = 0; i < Count; i++)
			{
				if (linked[i] || paths[i] == null)
				{
					continue;
				}
				RectangleF current = paths[i].GetBounds();
				float x = current.X;
				float width = current.Width;
				if (i < Count - 1 && paths[i + 1] != null)
				{
					RectangleF next = paths[i + 1].GetBounds();
					if (next.X > x)
					{
						float gap = next.X - x;
						// The width moves halfway toward the gap only when the gap is within 15%
						// of it: width 10 with the next segment 11 further on gives 10.5.
						if (gap < width * 1.15 && gap > width * 0.85)
						{
							width += (gap - width) * 0.5f;
						}
					}
				}
				paths[i].AddRectangle(new RectangleF(x, mergedBounds.Y, width, mergedBounds.Height));
			}
		}
		else if (mergedBounds.Width < minWidth * 1.5)
		{
			for (int i = 0; i < Count; i++)
			{
				if (linked[i] || paths[i] == null)
				{
					continue;
				}
				RectangleF current = paths[i].GetBounds();
				float y = current.Y;
				float height = current.Height;
				if (i < Count - 1 && paths[i + 1] != null)
				{
					RectangleF next = paths[i + 1].GetBounds();
					if (next.Y > y)
					{
						float gap = next.Y - y;
						if (gap < height * 1.15 && gap > height * 0.85)
						{
							height += (gap - height) * 0.5f;
						}
					}
				}
				paths[i].AddRectangle(new RectangleF(mergedBounds.X, y, mergedBounds.Width, height));
			}
		}
		// Every entry of segmentPaths is overwritten, including those of disabled segments, which
		// become null.
		Array.Copy(paths, 0, segmentPaths, 0, Count);
	}

	public PaddedBox BuildSegmentGeometry(int index)
	{
		if (index < 0 || index > glyphs.Length - 1)
		{
			return new PaddedBox();
		}
		// The last glyph, or a cache without a provider, uses the glyph's Owner box; otherwise
		// leading and advance are measured for the pair formed by this code and the next one.
		if (index >= glyphs.Length - 1 || provider == null)
		{
			return glyphs[index].Owner;
		}
		float leading = provider.MeasureLeading(glyphs[index].ReadCode(), glyphs[index + 1].ReadCode());
		float advance = provider.MeasureAdvance(glyphs[index].ReadCode(), glyphs[index + 1].ReadCode());
		return glyphs[index].HitTest(leading, advance);
	}

	public GraphicsPath GetSegmentClip(int index)
	{
		if (index >= 0 && index <= glyphs.Length - 1)
		{
			return glyphs[index].Path;
		}
		return new GraphicsPath();
	}

	public RectangleF GetSegmentBounds(int index)
	{
		return GetSegmentOutline(index).GetBounds();
	}

	public PointF GetPoint(int index)
	{
		// Index glyphs.Length is valid here and returns the end point, so valid indexes run from 0
		// to glyphs.Length.
		if (index == glyphs.Length)
		{
			return endPoint;
		}
		if (index < 0 || index > glyphs.Length - 1)
		{
			return default(PointF);
		}
		return glyphs[index].ReadPosition();
	}

	public float[] CopySegmentPoints(int start, int length, float[] points)
	{
		if (length < 0 || start < 0 || start + length > glyphs.Length + 1)
		{
			return new float[0];
		}
		if (points == null)
		{
			points = new float[length * 2];
		}
		// A range that reaches one past the last glyph writes the end point into the last x,y
		// pair: with 3 glyphs, start 1 and length 3 put glyphs 1 and 2 into points[0..3] and the
		// end point into points[4..5].
		if (start + length == glyphs.Length + 1)
		{
			length--;
			points[length * 2] = endPoint.X;
			points[length * 2 + 1] = endPoint.Y;
		}
		for (int i = start; i < start + length; i++)
		{
			PointF point = glyphs[i].ReadPosition();
			points[(i - start) * 2] = point.X;
			points[(i - start) * 2 + 1] = point.Y;
		}
		return points;
	}

	public GraphicsPath GetTranslatedPath(float dx, float dy)
	{
		Matrix matrix = new Matrix();
		matrix.Translate(dx, dy);
		// Works on the stored outline field itself, not on a copy and not through Outline, so
		// repeated calls add their offsets together.
		GraphicsPath path = outline;
		path.Transform(matrix);
		return path;
	}

	public void SetSegmentEnabled(int index, bool enabled)
	{
		// Nothing is reset when the state does not change; the index is not range-checked.
		if (enabled == segmentEnabled[index])
		{
			return;
		}
		outline = new GraphicsPath();
		bounds = default(RectangleF);
		combinedBounds = default(RectangleF);
		segmentEnabled[index] = enabled;
		segmentPaths[index] = null;
	}

	public bool IsSegmentEnabled(int index)
	{
		return segmentEnabled[index];
	}

	public int GetTotalTextLength(int start, int end)
	{
		int length = 0;
		if (start < 0)
		{
			start = 0;
		}
		if (end > glyphs.Length - 1)
		{
			end = glyphs.Length - 1;
		}
		for (int i = start; i <= end; i++)
		{
			GlyphRun glyph = glyphs[i];
			// A glyph whose code is -1 counts as one character; others add the length of their
			// text, so codes -1, 5, -1 with text "ab" for the middle glyph give 4.
			if (glyph.ReadCode() == -1)
			{
				length++;
			}
			else
			{
				string text = glyph.ReadText();
				length += text.Length;
			}
		}
		return length;
	}

	public void SetSegmentPoint(int index, PointF point)
	{
		if (index == glyphs.Length)
		{
			// Only the end point changes, so the cached outline and bounds are kept.
			endPoint = point;
			return;
		}
		if (index < 0 || index > glyphs.Length - 1)
		{
			return;
		}
		// Moving a glyph resets the outline, both bounds and that segment's path so that they are
		// computed again from the new position.
		outline = new GraphicsPath();
		bounds = default(RectangleF);
		glyphs[index].SetPosition(point);
		segmentPaths[index] = null;
		combinedBounds = default(RectangleF);
	}

	public void SetSegmentMatrix(int index, Matrix matrix)
	{
		if (index < 0 || index > glyphs.Length - 1)
		{
			return;
		}
		outline = new GraphicsPath();
		bounds = default(RectangleF);
		combinedBounds = default(RectangleF);
		glyphs[index].Transform = matrix;
		segmentPaths[index] = null;
	}
}
