/*
 * Splits text into lines and lays them out between pairs of guide lines, recording for each line
 * its guide pair and bounding box. The constructor takes the guides from a single multi-subpath
 * path on the canvas, flattened; otherwise it builds one straight pair along the top and bottom of
 * the box. DistributeLines then spreads the lines over the pairs, and ComputeLayout measures,
 * places and sizes them. They must run in that order, because placement reads the per-pair counts.
 * Guide pairs are stored flat, with subpath 2k above subpath 2k+1.
 */
using System;
using System.Drawing;

internal class TextLayout
{
	#region Fields

	private string[] lines;
	private DrawingSubpath[] segments;
	/// <summary>
	/// Number of lines given to each guide pair, filled by DistributeLines.
	/// </summary>
	private int[] linesPerSegment;
	/// <summary>
	/// Guide pair index for each line, filled by ComputeLayout.
	/// </summary>
	private int[] lineSegmentIndex;
	private RectangleF[] lineBounds;

	private bool isStraight;
	private TextFont font;
	private Choice423 alignment;
	private float maxLineWidth;
	private bool rightToLeft;

	private SizeF size = SizeF.Empty;

	#endregion Fields

	#region Constructors

	internal TextLayout(Choice423 alignment, string text,
			PathCanvas canvas,
			SizeF boxSize,
			TextFont font,
			bool rightToLeft)
	{
		this.alignment = alignment;

		this.font = font;
		this.rightToLeft = rightToLeft;

		string normalizedText = TextUtilities.NormalizeClosingQuotes(text);

		size = TextMeasurer.MeasureString(normalizedText, this.font, this.rightToLeft);

		// Empty entries are dropped, so blank lines vanish and consecutive breaks count as one.
		lines = normalizedText.Split(RtfConstants.LineBreaks.ToCharArray(),
			StringSplitOptions.RemoveEmptyEntries);

		// For right-to-left text the line order is reversed, so index 0 holds the last line.
		if (rightToLeft)
			Array.Reverse(lines);

		// Get bounds for wrapping
		DrawingPath path = canvas.ChildCount()
			== 1 ? (DrawingPath)canvas.GetChild(0) : null;

		// Only a lone path with more than one subpath supplies guides; a single subpath or several
		// paths fall back to the box edges.
		if (path != null && path.ChildCount() > 1)
		{
			DrawingPath flattened = BezierFlattener.Flatten(path, true);
			segments = new DrawingSubpath[flattened.ChildCount()];
			for (int i = 0; i < segments.Length; i++)
				segments[i] = (DrawingSubpath)flattened.GetChild(i);
		}
		else
		{
			segments = new DrawingSubpath[2];

			segments[0] = new DrawingSubpath();

			segments[0].Add(new PolylineSegment(
				PointF.Empty, new PointF(boxSize.Width, 0)));

			segments[1] = new DrawingSubpath();

			segments[1].Add(new PolylineSegment(new PointF(0, boxSize.Height),
				new PointF(boxSize.Width, boxSize.Height)));

			isStraight = true;
		}

		DistributeLines();
		ComputeLayout();
	}

	#endregion Constructors

	#region Methods

	internal int LineCount()
	{
		return lines.Length;
	}

	internal string GetLine(int index)
	{
		// An index past the end returns null; a negative index still throws.
		if (index > lines.Length - 1)
			return null;

		return lines[index];
	}

	internal int SegmentCount()
	{
		return segments.Length;
	}

	internal DrawingSubpath GetTopSegment(int lineIndex)
	{
		// Pair k occupies segments 2k (top) and 2k+1 (bottom).
		int segmentIndex = lineSegmentIndex[lineIndex] * 2;
		return segments[segmentIndex];
	}

	internal DrawingSubpath GetBottomSegment(int lineIndex)
	{
		int segmentIndex = lineSegmentIndex[lineIndex] * 2 + 1;
		return segments[segmentIndex];
	}

	internal RectangleF GetLineBounds(int lineIndex)
	{
		return lineBounds[lineIndex];
	}

	private int FirstSegmentLineCount()
	{
		if (linesPerSegment.Length != 0)
			return linesPerSegment[0];

		return 0;
	}

	/// <summary>
	/// Defines the number of strings that will be wrapped with each element of the path.
	/// </summary>
	private void DistributeLines()
	{
		int lineCount = lines.Length;
		// With an odd subpath count, the integer division leaves the last subpath out of the pair
		// count.
		int segmentCount = segments.Length / 2;
		// Sections may have different lengths. Lines must be distributed so that the larger part is located at first
		int remainder = lineCount % segmentCount;
		// Leftover lines go one each to the earliest pairs: 5 lines over 2 pairs gives remainder 1
		// and base 2, so the counts are [3, 2].
		int perSegment = (lineCount - remainder) / segmentCount;

		linesPerSegment = new int[segmentCount];

		for (int i = 0; i < linesPerSegment.Length; i++)
		{
			linesPerSegment[i] = perSegment;

			if (remainder > 0)
			{
				linesPerSegment[i]++;
				remainder--;
			}
		}
	}

	/// <summary>
	/// Computes the size of wrapping area and positions of text fragments
	/// </summary>
	private void ComputeLayout()
	{
		maxLineWidth = 0;
		int firstLineOfSegment = 0;
		int segmentIndex = 0;

		lineSegmentIndex = new int[lines.Length];
		lineBounds = new RectangleF[lines.Length];
		float top = 0;
		// Starting at float.MinValue lets the first line's top replace it; with no lines the
		// height becomes one line height.
		float maxTop = lines.Length == 0 ? 0 : float.MinValue;

		for (int i = 0; i < lines.Length; i++)
		{
			if (i > firstLineOfSegment + linesPerSegment[segmentIndex] - 1)
			{
				firstLineOfSegment += linesPerSegment[segmentIndex];
				segmentIndex++;
			}

			// Must be stored before GetLineTop, which compares it with the previous line's pair.
			lineSegmentIndex[i] = segmentIndex;
			SizeF lineSize = TextMeasurer.MeasureString(lines[i], font, rightToLeft);

			top = GetLineTop(i, top, lineSize);

			if (maxTop < top)
				maxTop = top;

			lineBounds[i] = new RectangleF(new PointF(GetLineLeft(lineSize.Width), top), lineSize);

			if (maxLineWidth < lineBounds[i].Width)
				maxLineWidth = lineBounds[i].Width;
		}

		// The width stays the whole-text measurement from the constructor; the height runs to the
		// lowest line top plus one line height.
		size = new SizeF(Size().Width, maxTop + font.LineHeight());
	}

	public static string Reverse(string str)
	{
		char[] charArray = str.ToCharArray();
		Array.Reverse(charArray);
		return new string(charArray);
	}

	/// <summary>
	/// Computes the horizontal location of current line
	/// </summary>
	private float GetLineLeft(float lineWidth)
	{
		switch (alignment)
		{
			case Choice423.Value3:
				// Value3 aligns the line to the right edge of the measured text width and Value1
				// centres it; any other value keeps it at 0.
				return Size().Width - lineWidth;

			case Choice423.Value1:
				return (Size().Width - lineWidth) / 2;
		}
		return 0;
	}

	/// <summary>
	/// Computes vertical location of current line
	/// </summary>
	private float GetLineTop(int lineIndex, float previousTop, SizeF lineSize)
	{
		int firstSegmentLines = FirstSegmentLineCount();
		int segmentIndex = lineSegmentIndex[lineIndex];

		// The first line of each pair starts at 0, or at half a line height when its pair has a
		// single line and the first pair has more.
		if (lineIndex == 0 || lineSegmentIndex[lineIndex] != lineSegmentIndex[lineIndex - 1])
		{
			if (linesPerSegment[segmentIndex] == 1 && firstSegmentLines > 1)
				return 0.5f * lineSize.Height;

			return 0;
		}

		float firstSegmentSteps = firstSegmentLines - 1;
		float segmentSteps = linesPerSegment[segmentIndex] - 1;

		// Spacing is stretched so each pair spans the same height as the first. With counts [3, 2]
		// and line height 10, pair 0 sits at 0, 10, 20, and pair 1 at 0 and 0 + 2 / 1 * 10 = 20.
		return previousTop + firstSegmentSteps / segmentSteps * lineSize.Height;
	}

	internal bool IsStraight() { return isStraight; }

	/// <summary>
	/// Returns size of wrapping area
	/// </summary>
	internal SizeF Size() { return size; }

	/// <summary>
	/// Returns width of the widest line
	/// </summary>
	internal float MaxLineWidth() { return maxLineWidth; }

	#endregion Methods
}
