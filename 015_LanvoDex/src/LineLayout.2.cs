/*
 * Lays out one run of spans inside a fixed available width. The constructor first trims trailing
 * non-word spans from the split lines and then measures what is left. AlignContent then either
 * shifts the spans so they start at a computed x, or stretches the spaces to fill the width.
 * BuildBox wraps the spans' nodes in a container, using Baseline and Height, which are set from
 * outside.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class LineLayout : ILineLayout
{
	private readonly double availableWidth;
	private readonly SpanList lines;
	private double currentLineDesiredWidth;
	private SpanList layoutLines;
	private double currentLineJustifiedRangeWidth;
	private bool isFinished;
	private double height;
	private double baseline;
	private readonly BasicLayoutTextCollection allText = new BasicLayoutTextCollection();

	public LineLayout(double availableWidth, SpanList lines)
	{
		this.lines = lines;
		this.availableWidth = availableWidth;
		// The order matters here, because Measure reads the layoutLines list that BuildLines
		// fills.
		this.BuildLines();
		this.Measure();
	}

	public SpanList Spans
	{
		get { return this.layoutLines; }
	}

	internal SpanList SourceSpans
	{
		get { return this.lines; }
	}

	public IBoxCollection Boxes
	{
		get { return this.allText; }
	}

	public bool IsFinished
	{
		get { return this.isFinished; }
		set { this.isFinished = value; }
	}

	public double Height
	{
		get { return this.height; }
		set { this.height = value; }
	}

	public double Baseline
	{
		get { return this.baseline; }
		set { this.baseline = value; }
	}

	public void AlignContent(TextAlignment textAlignment)
	{
		// Word widths plus space widths; with 100 available and a total of 80, Center starts at 10
		// and Right at 20.
		double totalWidth = this.currentLineDesiredWidth + this.currentLineJustifiedRangeWidth;
		switch (textAlignment)
		{
		case TextAlignment.Left:
			LocalAlignLinesLeft(0.0);
			break;
		case TextAlignment.Center:
			LocalAlignLinesLeft((this.availableWidth - totalWidth) / 2.0);
			break;
		case TextAlignment.Right:
			LocalAlignLinesLeft(this.availableWidth - totalWidth);
			break;
		case TextAlignment.Justified:
			// Only the justified case changes span widths; the other cases only move the spans.
			this.JustifyText();
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	public ContentNode BuildBox()
	{
		BoxContainer container = new BoxContainer();
		for (int i = 0; i < this.layoutLines.Count; i++)
		{
			Span span = (Span)this.layoutLines[i];
			container.AddChild((ContentNode)span.CreateNode());
		}
		container.Metrics = new BoxMetrics();
		// Baseline and Height are only ever set through their setters, so they must be assigned
		// before this call.
		container.Metrics.Set((float)this.Baseline, (float)this.Height);
		return container;
	}

	private void BuildLines()
	{
		this.layoutLines = this.lines.SplitLines;
		// Spans returns layoutLines, so this drops trailing spaces and breaks until a word is
		// last. If the run holds no words, the list ends up empty.
		while (this.Spans.HasItems)
		{
			Span last = (Span)this.layoutLines.GetLast();
			if (last.TextType == BasicLayoutSpanType.Word)
			{
				return;
			}
			this.layoutLines.RemoveLast(1);
		}
	}

	private void Measure()
	{
		this.currentLineDesiredWidth = 0.0;
		this.currentLineJustifiedRangeWidth = 0.0;
		this.allText.Clear();
		for (int i = 0; i < this.layoutLines.Count; i++)
		{
			Span span = (Span)this.layoutLines[i];
			switch (span.TextType)
			{
			case BasicLayoutSpanType.Word:
				// Words go into the justified-range total and spaces into the desired total, so
				// JustifyText can stretch only the spaces.
				this.currentLineJustifiedRangeWidth += span.Width;
				break;
			case BasicLayoutSpanType.Space:
				this.currentLineDesiredWidth += span.Width;
				break;
			case BasicLayoutSpanType.BreakLine:
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
		// The boxes take their text from the untrimmed source list, not from layoutLines.
		for (int i = 0; i < this.lines.Count; i++)
		{
			Span line = (Span)this.lines[i];
			this.allText.Add(line.Text);
		}
	}

	private void JustifyText()
	{
		// This is the scale for each space. With 100 available, 60 of words and 20 of spaces, the
		// scale is 2, so every space doubles.
		double num = (this.availableWidth - this.currentLineJustifiedRangeWidth) / this.currentLineDesiredWidth;
		double offsetX = 0.0;

		for (int i = 0; i < this.layoutLines.Count; i++)
		{
			Span span = (Span)this.layoutLines[i];
			span.Width = (span.TextType == BasicLayoutSpanType.Space) ? span.Width * num : span.Width;
			span.OffsetX = offsetX;
			// Each span starts where the previous span's JustifiedWidth ends.
			offsetX += span.JustifiedWidth;
		}
	}

	private void LocalAlignLinesLeft(double startX)
	{
		for (int i = 0; i < this.layoutLines.Count; i++)
		{
			Span span = (Span)this.layoutLines[i];
			span.OffsetX = startX;
			span.Width = span.Width;
			startX += span.JustifiedWidth;
		}
	}
}
