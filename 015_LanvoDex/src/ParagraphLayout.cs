/*
 * Lays out one paragraph element. Layout splits the element into spans and converts them into
 * width-fitted lines. Arrange advances the area by the space-before measure, places each line,
 * shifts it down by the style height, offsets the first line, then sets the space-after. Justify
 * and Transform act on the lines Layout produced.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ParagraphLayout : IGradientSource
{
	private readonly ElementCollectionBase element;

	private readonly IResourceSource2 resources;

	/// <summary>
	/// Stays null until Layout runs.
	/// </summary>
	private ArrayList lines;

	private ArrayList words;

	public ElementCollectionBase Context()
	{
		return element;
	}

	public ArrayList Lines()
	{
		return lines;
	}

	public ArrayList Words()
	{
		return words;
	}

	public ParagraphLayout(ElementCollectionBase element, IResourceSource2 resources)
	{
		this.element = element;
		this.resources = resources;
		// Starting empty lets Arrange, Justify and Transform run before Layout without iterating
		// anything.
		words = new ArrayList();
	}

	public void Layout(double width)
	{
		LayoutTokenizer tokenizer = new LayoutTokenizer();
		lines = tokenizer.BuildSpans(Context());
		IListTransformer transformer = resources.CreateTransformer();
		WidthProvider provider = new AxisEdgeLayout(Context().Style(), width);
		words = transformer.Transform(lines, provider);
	}

	public void Arrange(IParagraphArea dimensions)
	{
		double spaceBefore = Context().Style().Background().Measure(Context());
		dimensions.Advance(spaceBefore);
		for (int i = 0; i < words.Count; i++)
		{
			ITextSpacing line = (ITextSpacing)words[i];
			dimensions.Place(line, Context().Style().Outline());
			line.Top(line.Top() + Context().Style().Height());
		}
		ApplyFirstLineOffset();
		double spaceAfter = Context().Style().Underline().Measure(Context());
		dimensions.SetCurrentHeight(spaceAfter);
	}

	public PathElement2 Transform()
	{
		ChartSeriesElement series = new ChartSeriesElement();
		foreach (ITextSpacing line in words)
		{
			if (!line.IsEmpty())
			{
				series.Add(line.Style());
			}
		}
		return series;
	}

	public void Justify()
	{
		foreach (ITextSpacing line in words)
		{
			line.Alignment(Context().Style().Alignment());
		}
		// A justified paragraph's last line is forced to left alignment.
		if (words.Count > 0 && Context().Style().Alignment() == TextAlignment.Justified)
		{
			((ITextSpacing)words[words.Count - 1]).Alignment(TextAlignment.Left);
		}
	}

	private void ApplyFirstLineOffset()
	{
		if (words.Count == 0)
		{
			return;
		}
		ITextSpacing first = (ITextSpacing)words[0];
		// A negative width moves the first line up by the style height; otherwise it moves down by
		// the width, so a width of 10 adds 10 to its top.
		if (Context().Style().Width() < 0.0)
		{
			first.Top(first.Top() - Context().Style().Height());
			return;
		}
		first.Top(first.Top() + Context().Style().Width());
	}
}
