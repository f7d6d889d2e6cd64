/*
 * Holds a run of glyph entries and answers per-glyph queries about them: character indices,
 * positions, transforms, outline paths and metrics. Most queries range-check the index and return
 * an empty value (an empty path, a default point, -1 or an empty array) instead of throwing.
 * Positions are stored per entry, plus one extra end point just past the last glyph, so the point
 * queries also accept index Count(). When SetVisible, SetPoint and SetMatrix change an entry, they
 * reset the cached combined path, both bounds and that entry's segment path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class OutlineLayout : IGlyphSource
{
	/// <summary>
	/// One flag per entry. The constructor sets them all to true and only SetVisible changes them;
	/// the path-building methods skip hidden entries.
	/// </summary>
	private bool[] visible;

	/// <summary>
	/// Position just past the last glyph. GetOrigin and GetPoints return it for index Count().
	/// </summary>
	private PointF endPoint;

	/// <summary>
	/// Section seen by the previous ComputeBounds call, used to detect a repeated call with an
	/// equal section.
	/// </summary>
	private Section2 lastSection;

	private IScalableLabel label;

	private AttributeEntry[] entries;

	private Renderer renderTarget;

	private GraphicsPath combinedPath;

	private RectangleF bounds;

	private RectangleF layoutBounds;

	/// <summary>
	/// Per-entry cache of layout paths. RebuildSegmentPaths fills it and the mutators clear single
	/// slots.
	/// </summary>
	private GraphicsPath[] segmentPaths;

	[System.Runtime.CompilerServices.SpecialName]
	public IScalableLabel Label()
	{
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Renderer RenderTarget()
	{
		return renderTarget;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		if (entries == null)
		{
			return 0;
		}
		return entries.Length;
	}

	public int GetAdvance(int index)
	{
		// Valid indices are 0..Count()-1; anything else gives -1, otherwise the entry's character
		// index.
		if (index < 0 || index > entries.Length - 1)
		{
			return -1;
		}
		return entries[index].GetCharIndex();
	}

	public int[] GetCharIndices(int start, int count, int[] result)
	{
		if (count < 0)
		{
			return new int[0];
		}
		if (start < 0)
		{
			return new int[0];
		}
		// Copies the character indices of entries start..start+count-1 into result from offset 0.
		// For example, with 5 entries, start 2 and count 3 read entries 2 to 4, while start 3 and
		// count 3 return a new empty array instead of result.
		if (start + count > entries.Length)
		{
			return new int[0];
		}
		if (result == null)
		{
			result = new int[count];
		}
		for (int j = start; j < start + count; j++)
		{
			result[j - start] = entries[j].GetCharIndex();
		}
		return result;
	}

	public GraphicsPath GetLayoutPath(int index)
	{
		// The cache is rebuilt only when this slot is empty and the entry is visible. The index is
		// not range-checked, so it must lie in 0..Count()-1.
		if (segmentPaths[index] == null && visible[index])
		{
			RebuildSegmentPaths();
		}
		if (segmentPaths[index] == null)
		{
			return new GraphicsPath();
		}
		return segmentPaths[index];
	}

	public Matrix GetTransform(int index)
	{
		if (index < 0 || index > entries.Length - 1)
		{
			return new Matrix();
		}
		return entries[index].Transform;
	}

	public GraphicsPath GetPath(int index)
	{
		if (index < 0 || index > entries.Length - 1)
		{
			return new GraphicsPath();
		}
		return entries[index].Path;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF Bounds()
	{
		// An empty rectangle marks the cached bounds as stale; the mutators reset it to default.
		if (bounds.IsEmpty)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			for (int i = 0; i < Count(); i++)
			{
				GetLayoutPath(i);
			}
			bounds = graphicsPath.GetBounds();
		}
		return bounds;
	}

	public RectangleF ComputeBounds(AttributedText text)
	{
		text.GetCurrentChar();
		// Reads the section property stored under the key returned by PdfNamedAction.b. If it
		// equals the last section seen, the cached layoutBounds is returned unchanged.
		Section2 section = (Section2)text.GetProperty(PdfNamedAction.b("", 1));
		if (Section2.AreEqual(section, lastSection))
		{
			return layoutBounds;
		}
		if (layoutBounds.IsEmpty)
		{
			layoutBounds = default(RectangleF);
		}
		// Keeps a new Section2 built from this section for the next comparison.
		lastSection = new Section2(section);
		return layoutBounds;
	}

	private void RebuildSegmentPaths()
	{
		// With a label, ascent and descent come from a Metrics2 instance, and descent is made
		// positive.
		float ascent = 0f;
		float descent = 0f;
		if (label != null)
		{
			Metrics2 metrics = new Metrics2();
			ascent = metrics.GetAscent();
			descent = metrics.GetDescent();
			if (descent < 0f)
			{
				descent = -descent;
			}
		}
		// When no ascent came from the label, the tallest visible glyph sets the line: ascent is
		// minus its bounds' top and descent is the rest of its height. For example, bounds Y -8
		// and height 10 give ascent 8 and descent 2.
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
				GlyphMetrics3 layout = GetSegmentLayout(i);
				if (layout == null)
				{
					continue;
				}
				RectangleF layoutRect = layout.GetBounds();
				ascent = -layoutRect.Y;
				descent = layoutRect.Height - ascent;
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
		GraphicsPath[] array = new GraphicsPath[Count()];
		bool[] array2 = new bool[Count()];
		float widthLimit = -1f;
		float heightLimit = -1f;
		for (int i = 0; i < Count(); i++)
		{
			if (!visible[i])
			{
				array[i] = null;
				continue;
			}
			GetTransform(i);
			GlyphMetrics3 obj = GetSegmentLayout(i);
			RectangleF rectangleF = new RectangleF(0f, -ascent, obj.GetWidth(), ascent + descent);
			if (rectangleF.Y <= 0f && rectangleF.X <= 0f)
			{
				// Entry 0 sets the flag and later entries copy it from the previous entry. Entries
				// skipped as hidden leave their flag false, so a hidden entry stops the run for
				// the entries after it.
				if (i <= 0)
				{
					array2[i] = true;
				}
				else
				{
					array2[i] = array2[i - 1];
				}
			}
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		for (int j = 0; j < Count(); j++)
		{
			if (array[j] != null)
			{
				graphicsPath.AddRectangle(array[j].GetBounds());
			}
		}
		RectangleF bounds2 = graphicsPath.GetBounds();
		// If the union is shorter than 1.5 times heightLimit, the run is treated as horizontal and
		// each rectangle is stretched to the full union height. Otherwise the width test treats it
		// as vertical.
		if (bounds2.Height < heightLimit * 1.5)
		{
			for (int j = 0; j < Count(); j++)
			{
				if (array2[j] || array[j] == null)
				{
					continue;
				}
				RectangleF rect = array[j].GetBounds();
				float x = rect.X;
				float width = rect.Width;
				if (j < Count() - 1 && array[j + 1] != null)
				{
					RectangleF next = array[j + 1].GetBounds();
					if (next.X > x)
					{
						float gap = next.X - x;
						// Widens a cell halfway toward the next cell when the gap lies within 15%
						// of its width. For example, width 10 and the next cell 11 ahead give a
						// gap inside 8.5..11.5, so the width becomes 10.5.
						if (gap < width * 1.15 && gap > width * 0.85)
						{
							width += (gap - width) * 0.5f;
						}
					}
				}
				array[j].AddRectangle(new RectangleF(x, bounds2.Y, width, bounds2.Height));
			}
		}
		else if (bounds2.Width < widthLimit * 1.5)
		{
			for (int j = 0; j < Count(); j++)
			{
				if (array2[j] || array[j] == null)
				{
					continue;
				}
				RectangleF rect = array[j].GetBounds();
				float y = rect.Y;
				float height = rect.Height;
				if (j < Count() - 1 && array[j + 1] != null)
				{
					RectangleF next = array[j + 1].GetBounds();
					if (next.Y > y)
					{
						float gap = next.Y - y;
						// Same halfway rule as the horizontal case, applied to the height along Y.
						if (gap < height * 1.15 && gap > height * 0.85)
						{
							height += (gap - height) * 0.5f;
						}
					}
				}
				array[j].AddRectangle(new RectangleF(bounds2.X, y, bounds2.Width, height));
			}
		}
		// Overwrites every cache slot, including slots that were already filled.
		Array.Copy(array, 0, segmentPaths, 0, Count());
	}

	public OutlineLayout(IScalableLabel label, AttributeEntry[] entries, Renderer renderTarget)
	{
		this.label = label;
		this.entries = entries;
		this.renderTarget = renderTarget;
		combinedPath = new GraphicsPath();
		layoutBounds = default(RectangleF);
		bounds = default(RectangleF);
		// entries must not be null, because its length sizes both per-entry arrays.
		segmentPaths = new GraphicsPath[entries.Length];
		visible = new bool[entries.Length];
		// Marks every entry visible. With no entries the constructor returns here and endPoint
		// keeps its default value.
		int num = 0;
		while (true)
		{
			if (num >= entries.Length)
			{
				if (entries.Length > 0)
				{
					break;
				}
				return;
			}
			visible[num] = true;
			num++;
		}
		endPoint = entries[entries.Length - 1].GetPosition();
		// The end point is the last origin moved right by its advance X. For example, origin
		// (40,5) with advance (6,0) gives (46,5).
		endPoint = new PointF((float)(endPoint.X + entries[entries.Length - 1].GetAdvance().X), (float)endPoint.Y);
	}

	public GlyphMetrics3 GetSegmentLayout(int index)
	{
		if (index < 0 || index > entries.Length - 1)
		{
			return new GlyphMetrics3();
		}
		// The last entry, or any entry when there is no label, uses its stored metrics. Otherwise
		// spacing and sample are taken from the label for this character and the next one, and the
		// metrics are adjusted by them.
		if (index >= entries.Length - 1 || label == null)
		{
			return entries[index].Metrics;
		}
		float spacing = label.Spacing(entries[index].GetCharIndex(), entries[index + 1].GetCharIndex());
		float sample = label.Sample(entries[index].GetCharIndex(), entries[index + 1].GetCharIndex());
		return entries[index].GetAdjustedMetrics(spacing, sample);
	}

	public GraphicsPath GetSegmentPath(int index)
	{
		if (index < 0 || index > entries.Length - 1)
		{
			return new GraphicsPath();
		}
		return entries[index].Path;
	}

	public RectangleF GetBounds2(int index)
	{
		return GetLayoutPath(index).GetBounds();
	}

	public PointF GetOrigin(int index)
	{
		// Index Count() is valid and is checked before the range test.
		if (index == entries.Length)
		{
			return endPoint;
		}
		if (index < 0 || index > entries.Length - 1)
		{
			return default(PointF);
		}
		return entries[index].GetPosition();
	}

	public float[] GetPoints(int start, int count, float[] result)
	{
		if (count < 0)
		{
			return new float[0];
		}
		if (start < 0)
		{
			return new float[0];
		}
		// start+count may reach Count()+1 because the end point counts as one extra position. In
		// that case the final x,y pair comes from endPoint and count drops by one. For example,
		// with 3 entries, start 2 and count 2 put endPoint in result[2..3] and entry 2 in
		// result[0..1].
		if (start + count > entries.Length + 1)
		{
			return new float[0];
		}
		if (result == null)
		{
			result = new float[count * 2];
		}
		if (start + count == entries.Length + 1)
		{
			count--;
			result[count * 2] = (float)endPoint.X;
			result[count * 2 + 1] = (float)endPoint.Y;
		}
		for (int j = start; j < start + count; j++)
		{
			PointF pointF = entries[j].GetPosition();
			result[(j - start) * 2] = (float)pointF.X;
			result[(j - start) * 2 + 1] = (float)pointF.Y;
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GraphicsPath CombinedPath()
	{
		// Built only when the field is null, from the paths of visible entries, added without
		// connecting figures.
		if (combinedPath == null)
		{
			combinedPath = new GraphicsPath();
			for (int j = 0; j < entries.Length; j++)
			{
				if (visible[j])
				{
					GraphicsPath path = entries[j].Path;
					if (path != null)
					{
						combinedPath.AddPath(path, false);
					}
				}
			}
		}
		return combinedPath;
	}

	public GraphicsPath GetTranslatedPath(float dx, float dy)
	{
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
		matrix.Translate(dx, dy);
		// Transforms the stored combined path itself and returns that same object, so repeated
		// calls add up and later CombinedPath calls return the moved path.
		GraphicsPath graphicsPath = combinedPath;
		graphicsPath.Transform(matrix);
		return graphicsPath;
	}

	public void SetVisible(int index, bool value)
	{
		// Does nothing when the value is unchanged, so the caches survive.
		if (value == visible[index])
		{
			return;
		}
		combinedPath = new GraphicsPath();
		layoutBounds = default(RectangleF);
		bounds = default(RectangleF);
		visible[index] = value;
		segmentPaths[index] = null;
	}

	public bool IsVisible(int index)
	{
		return visible[index];
	}

	public int GetTextLength(int start, int end)
	{
		// Counts over the inclusive range start..end, clamped to valid indices. Entries with a
		// character index add their text length and entries with -1 add one; for example, texts
		// "ab" and "c" plus one -1 entry total 4.
		int num2 = 0;
		if (start < 0)
		{
			start = 0;
		}
		if (end > entries.Length - 1)
		{
			end = entries.Length - 1;
		}
		for (int j = start; j <= end; j++)
		{
			AttributeEntry entry = entries[j];
			if (entry.GetCharIndex() != -1)
			{
				string text = entry.GetText();
				num2 += text.Length;
			}
			else
			{
				num2++;
			}
		}
		return num2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF CombinedBounds()
	{
		return CombinedPath().GetBounds();
	}

	public void SetPoint(int index, PointF point)
	{
		// Index Count() only moves the end point and leaves the caches alone. Other indices
		// outside 0..Count()-1 are ignored.
		if (index == entries.Length)
		{
			endPoint = point;
			return;
		}
		if (index < 0)
		{
			return;
		}
		if (index <= entries.Length - 1)
		{
			combinedPath = new GraphicsPath();
			layoutBounds = default(RectangleF);
			entries[index].MoveTo(point);
			segmentPaths[index] = null;
			bounds = default(RectangleF);
		}
	}

	public void SetMatrix(int index, System.Drawing.Drawing2D.Matrix matrix)
	{
		if (index < 0 || index > entries.Length - 1)
		{
			return;
		}
		combinedPath = new GraphicsPath();
		layoutBounds = default(RectangleF);
		bounds = default(RectangleF);
		entries[index].Transform = matrix;
		segmentPaths[index] = null;
	}
}
