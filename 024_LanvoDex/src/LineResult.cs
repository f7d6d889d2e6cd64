/*
 * Lays out one line of text spans. The constructor clones the spans and strips trailing non-word
 * spans from the clone, then sums word and space widths over that clone while folding every
 * original span's bounds into Lines. AlignText then places the trimmed spans: left, center and
 * right shift them all from one starting offset, while justified widens only the spaces.
 * CreateGeometry gathers the trimmed spans' elements into a group and positions it at Indent and a
 * vertical offset.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

using System;

internal class LineResult : TextLine
{
	private readonly MutablePoint lines = new MutablePoint();

	private readonly double maxWidth;

	private readonly SpanList sourceSpans;

	private readonly IResultProvider resultProvider;

	private readonly LayoutBase layout;

	private double spaceWidth;

	private SpanList currentSpans;

	private double wordWidth;

	private bool hasPendingBreak;

	private bool isComplete;

	private double lineOffset;

	private double indent;

	public LineResult(double maxWidth, SpanList spans) : this(maxWidth, spans, (IResultProvider)null, (LayoutBase)null)
	{
	}

	public LineResult(double maxWidth, SpanList spans, IResultProvider resultProvider, LayoutBase layout)
	{
		this.resultProvider = resultProvider;
		this.layout = layout;
		sourceSpans = spans;
		this.maxWidth = maxWidth;
		// Trimming must run first because MeasureSpans reads currentSpans, which the trim creates.
		TrimTrailingSpans();
		MeasureSpans();
	}

	public SpanList CurrentSpans
	{
		get { return currentSpans; }
	}

	internal SpanList Spans
	{
		get { return sourceSpans; }
	}

	public bool HasPendingBreak
	{
		get { return hasPendingBreak; }
		set { hasPendingBreak = value; }
	}

	/// <summary>
	/// Example for Center: start 10 and end 110 give 100 available; 60 used (words plus kept
	/// spaces) gives a first offset of 20.
	/// </summary>
	public void AlignText(TextAlignment alignment, double start, double end)
	{
		Indent = start;
		double available = end - start;
		double used = spaceWidth + wordWidth;
		switch (alignment)
		{
			case TextAlignment.Left:
				ApplyOffset(0.0);
				break;
			case TextAlignment.Center:
				ApplyOffset((available - used) / 2.0);
				break;
			case TextAlignment.Right:
				ApplyOffset(available - used);
				break;
			case TextAlignment.Justified:
				Justify(available);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Scales every space by one factor so that words plus scaled spaces fill width: with width
	/// 100, words 80 and spaces 10, the factor is 2 and the spaces become 20.
	/// </summary>
	private void Justify(double width)
	{
		double factor = (width - wordWidth) / spaceWidth;
		double offset = 0.0;
		for (int i = 0; i < currentSpans.Count(); i++)
		{
			LayoutSpan span = (LayoutSpan)currentSpans.GetItem(i);
			span.SetWidth((span.GetSpanType() == BasicLayoutSpanType.Space) ? (span.GetWidth() * factor) : span.GetWidth());
			span.SetOffset(offset);
			offset += span.GetAdvance();
		}
	}

	public ContentElement CreateGeometry()
	{
		ShapeGroup2 group = new ShapeGroup2();
		for (int i = 0; i < currentSpans.Count(); i++)
		{
			LayoutSpan span = (LayoutSpan)currentSpans.GetItem(i);
			group.Add((ContentElement)span.GetElement());
		}
		group.SetTransform(new TransformMatrix3());
		// Only for a TextLineLayouter with a RectangleProvider on a line whose offset is within
		// 0.005 of zero does the top of the provider's first item decide the vertical position.
		if (layout is TextLineLayouter && resultProvider is RectangleProvider && CompareWithTolerance(LineOffset, 0.0, 0.005) == 0)
		{
			float top = (float)(resultProvider as RectangleProvider).Release().GetItems()[0].GetTop();
			if (CompareWithTolerance((double)top, 0.0, 0.005) > 0)
			{
				// A top above zero is placed with the Y of the accumulated span bounds added to
				// it.
				group.GetPosition().Set((float)Indent, top + (float)Lines.GetY());
				return group;
			}
		}
		group.GetPosition().Set((float)Indent, (float)LineOffset);
		return group;
	}

	public Point2 Lines
	{
		get { return lines; }
	}

	public bool IsComplete
	{
		get { return isComplete; }
		set { isComplete = value; }
	}

	public double LineOffset
	{
		get { return lineOffset; }
		set { lineOffset = value; }
	}

	public double Indent
	{
		get { return indent; }
		set { indent = value; }
	}

	/// <summary>
	/// Widths come from the trimmed copy, so trailing spaces never count toward the used width, but
	/// Lines takes the bounds of all the original spans.
	/// </summary>
	private void MeasureSpans()
	{
		spaceWidth = 0.0;
		wordWidth = 0.0;
		lines.Reset();
		for (int i = 0; i < currentSpans.Count(); i++)
		{
			LayoutSpan span = (LayoutSpan)currentSpans.GetItem(i);
			switch (span.GetSpanType())
			{
				case BasicLayoutSpanType.Word:
					wordWidth += span.GetWidth();
					break;
				case BasicLayoutSpanType.Space:
					spaceWidth += span.GetWidth();
					break;
				case BasicLayoutSpanType.BreakLine:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		for (int j = 0; j < sourceSpans.Count(); j++)
		{
			LayoutSpan span = (LayoutSpan)sourceSpans.GetItem(j);
			lines.Include(span.GetBounds());
		}
	}

	private void ApplyOffset(double offset)
	{
		for (int i = 0; i < currentSpans.Count(); i++)
		{
			LayoutSpan span = (LayoutSpan)currentSpans.GetItem(i);
			span.SetOffset(offset);
			span.SetWidth(span.GetWidth());
			offset += span.GetAdvance();
		}
	}

	/// <summary>
	/// Pops from the end until a word is last: [Word, Space, BreakLine] becomes [Word], and a list
	/// without words becomes empty.
	/// </summary>
	private void TrimTrailingSpans()
	{
		currentSpans = sourceSpans.Clone();
		while (CurrentSpans.HasItems())
		{
			LayoutSpan last = (LayoutSpan)currentSpans.GetLast();
			if (last.GetSpanType() == BasicLayoutSpanType.Word)
			{
				return;
			}
			currentSpans.RemoveLast(1);
		}
	}

	/// <summary>
	/// Returns 0 when the gap is strictly under tolerance, else 1 or -1 by sign; 0.004 against 0
	/// with tolerance 0.005 gives 0.
	/// </summary>
	public static sbyte CompareWithTolerance(float value, float other, float tolerance)
	{
		if (Math.Abs(value - other) < tolerance)
		{
			return 0;
		}
		if (value > other)
		{
			return 1;
		}
		return -1;
	}

	public static sbyte CompareWithTolerance(double value, double other, double tolerance)
	{
		if (Math.Abs(value - other) < tolerance)
		{
			return 0;
		}
		if (value > other)
		{
			return 1;
		}
		return -1;
	}
}
