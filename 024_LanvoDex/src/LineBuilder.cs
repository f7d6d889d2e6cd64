/*
 * Splits layout spans into TextLineLayout lines. For each line, Build reads a fresh width from the
 * WidthProvider and then runs TryTakeBreak, TryFillLine and SkipSpaces in order. AddLine then cuts
 * the spans from LineStartIndex to SpanIndex into a line. The protected fields hold the shared
 * cursor, and the virtual steps can be overridden.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
internal class LineBuilder : LayoutNode {
	protected readonly LayoutContext2 Context;
	protected double CurrentWidth;
	protected int SpanIndex;
	protected double MaxWidth;
	protected ArrayList Lines;
	protected ArrayList Spans;
	protected int LineStartIndex;
	public LineBuilder() : this(null)
	{
	}
	public LineBuilder(LayoutContext2 context)
	{
		Context = context;
	}

	public ArrayList Build(ArrayList spans, WidthProvider widthProvider)
	{
		Reset(spans);
		while (SpanIndex < Spans.Count)
		{
			MaxWidth = widthProvider.__n5feceb66ffc86f38d952786c();
			// The short-circuit means a break taken by TryTakeBreak skips both other steps.
			// SkipSpaces runs only after an overflow or at the end of the spans.
			if (!TryTakeBreak() && !TryFillLine())
			{
				SkipSpaces();
			}
			AddLine();
		}
		return Lines;
	}

	protected virtual void Reset(ArrayList spans)
	{
		Lines = new ArrayList();
		Spans = spans;
		LineStartIndex = 0;
		SpanIndex = 0;
		CurrentWidth = 0d;
	}

	private void AddLine()
	{
		SpanCollection lineSpans = new SpanCollection(Spans);
		lineSpans.ahen(LineStartIndex);
		lineSpans.aher(SpanIndex);
		TextLineLayout line = new TextLineLayout(MaxWidth, lineSpans, Context, this);
		Lines.Add(line);
		LineStartIndex = SpanIndex;
		CurrentWidth = 0d;
	}

	/// <summary>
	/// Consumes leading spaces and then exactly one more span, whatever its width, so every line
	/// advances. For example, with width 10 and spans word 6, space 1, word 5, this step takes the
	/// 6.
	/// </summary>
	protected virtual bool TryTakeBreak()
	{
		while (SpanIndex < Spans.Count)
		{
			LayoutSpan span = (LayoutSpan)Spans[SpanIndex];
			CurrentWidth += span.__ne7f6c011776e8db7cd330b54();
			if (span.__n670671cd97404156226e5079() == BasicLayoutSpanType.BreakLine)
			{
				SpanIndex++;
				return true;
			}
			if (span.__n670671cd97404156226e5079() != BasicLayoutSpanType.Space)
			{
				SpanIndex++;
				return false;
			}
			SpanIndex++;
		}
		return false;
	}

	protected virtual bool TryFillLine()
	{
		while (SpanIndex < Spans.Count)
		{
			LayoutSpan span = (LayoutSpan)Spans[SpanIndex];
			if (span.__n670671cd97404156226e5079() == BasicLayoutSpanType.BreakLine)
			{
				SpanIndex++;
				return true;
			}
			// An overflowing span is left for the next line. In the example, the space brings the
			// width to 7, and the 5-wide word would reach 12, so the line ends before it.
			if (Overflows(span.__ne7f6c011776e8db7cd330b54()))
			{
				return false;
			}
			CurrentWidth += span.__ne7f6c011776e8db7cd330b54();
			SpanIndex++;
		}
		return false;
	}

	protected virtual void SkipSpaces()
	{
		while (SpanIndex < Spans.Count)
		{
			LayoutSpan span = (LayoutSpan)Spans[SpanIndex];
			if (span.__n670671cd97404156226e5079() != BasicLayoutSpanType.Space)
			{
				return;
			}
			CurrentWidth += span.__ne7f6c011776e8db7cd330b54();
			SpanIndex++;
		}
	}

	protected virtual bool Overflows(double width)
	{
		return CurrentWidth + width > MaxWidth;
	}
}
